/*
 * Builds the server-side control tree for an information bar. The bar has a header of item
 * counters, a selection counter, a row of paging buttons and a long row of action groups, and most
 * of it starts out hidden by CSS class. ASP.NET calls FrameworkInitialize, which runs
 * BuildControlTree, and that calls one Build method per region in render order. Each Build method
 * creates its controls, stores them in named fields of this class, and returns one wrapper
 * element. Raw markup between controls is added as literal text through Append, while the static
 * factories Element, Span, ActionButton, Divider and Icon create the elements themselves.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX
{
    /// <summary>
    /// Subclasses the InfoBar type of the same name in the parent namespace and supplies its markup
    /// in code. Every field assigned below still holds its built control after construction, so
    /// parts of the bar can be shown, hidden or filled through those fields.
    /// </summary>
    public class InfoBar : Dravobex.ASPNET.Controls.MaterialDesign.Components.InfoBar
    {
        /// <summary>
        /// Line break plus 4, 8, 12 or 16 spaces, written between controls as literal text so the
        /// rendered HTML keeps its nesting indentation. They add only whitespace text nodes and
        /// have no effect on which elements exist.
        /// </summary>
        private const string Indent4 = "\r\n    ";
        private const string Indent8 = "\r\n        ";
        private const string Indent12 = "\r\n            ";
        private const string Indent16 = "\r\n                ";
        /// <summary>
        /// Starting class of every group wrapper built below, so each group renders hidden until
        /// its class attribute is changed.
        /// </summary>
        private const string HiddenContainerClass = "__infobar_actionbutton_container_hidden";
        /// <summary>
        /// Button classes: most buttons start with VisibleButtonClass, so whether they show depends
        /// on their wrapper's class. The export and download buttons start with HiddenButtonClass
        /// and need their own class changed as well.
        /// </summary>
        private const string VisibleButtonClass = "__infobar_actionbutton_visible";
        private const string HiddenButtonClass = "__infobar_actionbutton_hidden";
        private const string TextOnlyButtonClass = "__infobar_actionbutton_textonly";
        /// <summary>
        /// Shared inline style for the 18px icons. The approve, reject, view and export icons pass
        /// their own style strings instead.
        /// </summary>
        private const string IconStyle = "width:18px;padding-top:1px;";

        /// <summary>
        /// Static, so it is shared by every instance in the application domain; the first
        /// constructor call sets it and later calls find it already true.
        /// </summary>
        private static bool initialized;

        public InfoBar()
        {
            // Gives the control its template path. ASP.NET derives TemplateSourceDirectory, and
            // with it the resolution of relative URLs, from this value.
            AppRelativeVirtualPath = "~/MaterialDesign/Components/InfoBar.ascx";
            if (!initialized)
            {
                initialized = true;
            }
        }

        /// <summary>
        /// Casts the current context's profile. It throws InvalidCastException if the configured
        /// profile is of another type, and it needs a live HttpContext.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile
        {
            get
            {
                return (System.Web.Profile.DefaultProfile)Context.Profile;
            }
        }

        /// <summary>
        /// Returns the HttpApplication that is serving the current request, taken from the same
        /// Context.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance
        {
            get
            {
                return Context.ApplicationInstance;
            }
        }

        /// <summary>
        /// ASP.NET calls this before Init, so the whole tree exists before any lifecycle event,
        /// view-state loading or lookup by ID. The base call must run first so that framework setup
        /// happens before children are added.
        /// </summary>
        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            BuildControlTree();
        }

        private void BuildControlTree()
        {
            // Static mode makes every ID set below render exactly as written, with no
            // naming-container prefix. Putting two instances on one page would therefore repeat
            // every id.
            ClientIDMode = ClientIDMode.Static;

            // Kept in a field and placed inside literal markup. The number span next to it is
            // plain literal text, not a server control, so only this text span can be reached from
            // code.
            __infobar_secondaryinfo_numberselected_text = Span("__infobar_secondaryinfo_numberselected_text", "Selected");

            // Child order here is render order. The Build calls run left to right while the
            // arguments are evaluated, so the fields are assigned in this order as well. A new
            // group renders only if it is added to this list, and the Indent8 strings between
            // groups only add whitespace.
            Append(this,
                "\r\n\r\n<!-- INFOBAR -->\r\n<div id=\"__infobar\" class=\"noselect\">\r\n    ",
                BuildPrimaryInfo(),
                "\r\n    <div id=\"__infobar_secondaryinfo\">\r\n        <div id=\"__infobar_secondaryinfo_numberselected\" class=\"__infobar_secondaryinfo_numberselected_hidden\">\r\n            <span id=\"__infobar_secondaryinfo_numberselected_number\"></span>\r\n            ",
                __infobar_secondaryinfo_numberselected_text,
                "\r\n        </div>\r\n    </div>\r\n    <div id=\"__infobar_primaryactions\">\r\n        ",
                BuildPdfStreamingActions(),
                "\r\n    </div>\r\n    <div id=\"__infobar_actions\">\r\n        ",
                BuildLeftSideText(), Indent8,
                BuildSignaturesAwaiting(), Indent8,
                BuildAdmin(), Indent8,
                BuildReview(), Indent8,
                BuildHistory(), Indent8,
                BuildChangePacket(), Indent8,
                BuildFilter(), Indent8,
                BuildSort(), Indent8,
                BuildCopy(), Indent8,
                BuildCut(), Indent8,
                BuildPaste(), Indent8,
                BuildSelectAllNone(), Indent8,
                BuildItemName(), Indent8,
                BuildApproveReject(), Indent8,
                BuildPrevNext(), Indent8,
                BuildChangeView(), Indent8,
                BuildExportResultsOrDownload(), Indent8,
                BuildRightSideText(),
                "\r\n    </div>\r\n</div>");
        }

        /// <summary>
        /// Header block: a hidden form input followed by both counter layouts. The whole block
        /// starts with the _hidden variant of its class, so neither layout shows until that class
        /// changes.
        /// </summary>
        private HtmlGenericControl BuildPrimaryInfo()
        {
            __infobar_primaryinfo_version = new HtmlInputHidden();
            ((IAttributeAccessor)__infobar_primaryinfo_version).SetAttribute("type", "hidden");
            __infobar_primaryinfo_version.ID = "__infobar_primaryinfo_version";
            // HtmlInputHidden posts Value back with the form, so "1" is only the value sent on the
            // first render.
            __infobar_primaryinfo_version.Value = "1";

            __infobar_primaryinfo = Element("div", "__infobar_primaryinfo", "__infobar_primaryinfo_hidden");
            Append(__infobar_primaryinfo,
                Indent8,
                __infobar_primaryinfo_version,
                Indent8,
                BuildPrimaryInfoV1(),
                Indent8,
                BuildPrimaryInfoV2(),
                Indent4);
            return __infobar_primaryinfo;
        }

        /// <summary>
        /// First counter layout: two divs, each holding a literal number span that starts at 0 and
        /// a server span with label text. Only the label spans and the two divs are server
        /// controls. Both labels start as "Visible".
        /// </summary>
        private HtmlGenericControl BuildPrimaryInfoV1()
        {
            __infobar_primaryinfo_numbertotal_text = Span("__infobar_primaryinfo_numbertotal_text", "Visible");
            __infobar_primaryinfo_numbertotal = Element("div", "__infobar_primaryinfo_numbertotal", null);
            Append(__infobar_primaryinfo_numbertotal,
                Indent16 + "<span id=\"__infobar_primaryinfo_numbertotal_number\">0</span>" + Indent16,
                __infobar_primaryinfo_numbertotal_text,
                Indent12);

            __infobar_primaryinfo_numbervisible_text = Span("__infobar_primaryinfo_numbervisible_text", "Visible");
            __infobar_primaryinfo_numbervisible = Element("div", "__infobar_primaryinfo_numbervisible", null);
            Append(__infobar_primaryinfo_numbervisible,
                Indent16 + "<span id=\"__infobar_primaryinfo_numbervisible_number\">0</span>" + Indent16,
                __infobar_primaryinfo_numbervisible_text,
                Indent12);

            __infobar_primaryinfo_v1 = Element("div", "__infobar_primaryinfo_v1", null);
            Append(__infobar_primaryinfo_v1,
                Indent12, __infobar_primaryinfo_numbertotal,
                Indent12, __infobar_primaryinfo_numbervisible,
                Indent8);
            return __infobar_primaryinfo_v1;
        }

        /// <summary>
        /// Second counter layout: folder and file rows. Each row has a literal number span starting
        /// at 0, then empty server spans for a separator, a total number and a total label, all to
        /// be filled later. A literal separator div sits between the two rows.
        /// </summary>
        private HtmlGenericControl BuildPrimaryInfoV2()
        {
            __infobar_primaryinfo_v2_foldersfractionseparator = Span("__infobar_primaryinfo_v2_foldersfractionseparator", null);
            __infobar_primaryinfo_v2_folderstotal_number = Span("__infobar_primaryinfo_v2_folderstotal_number", null);
            __infobar_primaryinfo_v2_folderstotal_text = Span("__infobar_primaryinfo_v2_folderstotal_text", null);
            __infobar_primaryinfo_v2_foldersvisible = Element("div", "__infobar_primaryinfo_v2_foldersvisible", null);
            Append(__infobar_primaryinfo_v2_foldersvisible,
                Indent16 + "<span id=\"__infobar_primaryinfo_v2_foldersvisible_number\">0</span>" + Indent16,
                __infobar_primaryinfo_v2_foldersfractionseparator,
                Indent16, __infobar_primaryinfo_v2_folderstotal_number,
                Indent16, __infobar_primaryinfo_v2_folderstotal_text,
                Indent12);

            // Same shape as the folder row above; the file label span's ID carries an extra
            // "_number" segment, and that ID renders as written.
            __infobar_primaryinfo_v2_filesfractionseparator = Span("__infobar_primaryinfo_v2_filesfractionseparator", null);
            __infobar_primaryinfo_v2_filestotal_number = Span("__infobar_primaryinfo_v2_filestotal_number", null);
            __infobar_primaryinfo_v2_filestotal_number_text = Span("__infobar_primaryinfo_v2_filestotal_number_text", null);
            __infobar_primaryinfo_v2_filesvisible = Element("div", "__infobar_primaryinfo_v2_filesvisible", null);
            Append(__infobar_primaryinfo_v2_filesvisible,
                Indent16 + "<span id=\"__infobar_primaryinfo_v2_filesvisible_number\">0</span>" + Indent16,
                __infobar_primaryinfo_v2_filesfractionseparator,
                Indent16, __infobar_primaryinfo_v2_filestotal_number,
                Indent16, __infobar_primaryinfo_v2_filestotal_number_text,
                Indent12);

            __infobar_primaryinfo_v2 = Element("div", "__infobar_primaryinfo_v2", null);
            Append(__infobar_primaryinfo_v2,
                Indent12, __infobar_primaryinfo_v2_foldersvisible,
                Indent12 + "<div id=\"__infobar_primaryinfo_v2_visibleitemsseparator\"></div>" + Indent12,
                __infobar_primaryinfo_v2_filesvisible,
                Indent8);
            return __infobar_primaryinfo_v2;
        }

        /// <summary>
        /// Six text buttons with a divider between each pair, giving 6 buttons and 5 dividers. The
        /// buttons carry the visible class, so the hidden container alone decides whether the row
        /// shows.
        /// </summary>
        private HtmlGenericControl BuildPdfStreamingActions()
        {
            __infobar_previous5_text = Span("__infobar_previous5_text", "Previous 5");
            __infobar_previous5 = ActionButton("__infobar_previous5", VisibleButtonClass, __infobar_previous5_text);

            __infobar_previouspage_text = Span("__infobar_previouspage_text", "Previous Page");
            __infobar_previouspage = ActionButton("__infobar_previouspage", VisibleButtonClass, __infobar_previouspage_text);

            __infobar_nextpage_text = Span("__infobar_nextpage_text", "Next Page");
            __infobar_nextpage = ActionButton("__infobar_nextpage", VisibleButtonClass, __infobar_nextpage_text);

            __infobar_next5_text = Span("__infobar_next5_text", "Next 5");
            __infobar_next5 = ActionButton("__infobar_next5", VisibleButtonClass, __infobar_next5_text);

            __infobar_range_text = Span("__infobar_range_text", "Range");
            __infobar_range = ActionButton("__infobar_range", VisibleButtonClass, __infobar_range_text);

            __infobar_original_text = Span("__infobar_original_text", "Original");
            __infobar_original = ActionButton("__infobar_original", VisibleButtonClass, __infobar_original_text);

            __infobar_primaryactions_container_pdfstreaming = Element("div", "__infobar_primaryactions_container_pdfstreaming", HiddenContainerClass);
            // Divider() is called once per slot because a control can have only one parent;
            // reusing a single image would move it instead of repeating it.
            Append(__infobar_primaryactions_container_pdfstreaming,
                Indent12, __infobar_previous5,
                Indent12, Divider(),
                Indent12, __infobar_previouspage,
                Indent12, Divider(),
                Indent12, __infobar_nextpage,
                Indent12, Divider(),
                Indent12, __infobar_next5,
                Indent12, Divider(),
                Indent12, __infobar_range,
                Indent12, Divider(),
                Indent12, __infobar_original,
                Indent8);
            return __infobar_primaryactions_container_pdfstreaming;
        }

        /// <summary>
        /// Text-only button followed by a divider, so the divider sits to the right of the text.
        /// Most of the icon groups below put their divider first instead.
        /// </summary>
        private HtmlGenericControl BuildLeftSideText()
        {
            __infobar_actionbutton_leftsidetextwithdivider_text = Span("__infobar_actionbutton_leftsidetextwithdivider_text", null);
            __infobar_actionbutton_leftsidetextwithdivider = ActionButton("__infobar_actionbutton_leftsidetextwithdivider", TextOnlyButtonClass, __infobar_actionbutton_leftsidetextwithdivider_text);

            __infobar_container_leftsidetextwithdivider = Element("div", "__infobar_container_leftsidetextwithdivider", HiddenContainerClass);
            Append(__infobar_container_leftsidetextwithdivider,
                Indent12, __infobar_actionbutton_leftsidetextwithdivider,
                Indent12, Divider(),
                Indent8);
            return __infobar_container_leftsidetextwithdivider;
        }

        /// <summary>
        /// Icon groups like this one, and admin, review, history, copy, cut and paste below, share
        /// one pattern: an Icon inside an ActionButton with the visible class, placed after a
        /// divider inside a hidden container.
        /// </summary>
        private HtmlGenericControl BuildSignaturesAwaiting()
        {
            __infobar_actionbutton_signatures_awaiting_image = Icon("__infobar_actionbutton_signatures_awaiting_image", "~/images/md/icons/action_signatures_awaiting.svg", IconStyle, "Admin");
            __infobar_actionbutton_signatures_awaiting = ActionButton("__infobar_actionbutton_signatures_awaiting", VisibleButtonClass, __infobar_actionbutton_signatures_awaiting_image);

            __infobar_actionbutton_container_signatures_awaiting = Element("div", "__infobar_actionbutton_container_signatures_awaiting", HiddenContainerClass);
            Append(__infobar_actionbutton_container_signatures_awaiting,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_signatures_awaiting,
                Indent8);
            return __infobar_actionbutton_container_signatures_awaiting;
        }

        private HtmlGenericControl BuildAdmin()
        {
            __infobar_actionbutton_admin_image = Icon("__infobar_actionbutton_admin_image", "~/images/md/icon_infobar_admin.svg", IconStyle, "Admin");
            __infobar_actionbutton_admin = ActionButton("__infobar_actionbutton_admin", VisibleButtonClass, __infobar_actionbutton_admin_image);

            __infobar_actionbutton_container_admin = Element("div", "__infobar_actionbutton_container_admin", HiddenContainerClass);
            Append(__infobar_actionbutton_container_admin,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_admin,
                Indent8);
            return __infobar_actionbutton_container_admin;
        }

        private HtmlGenericControl BuildReview()
        {
            __infobar_actionbutton_review_image = Icon("__infobar_actionbutton_review_image", "~/images/md/icon_infobar_review.svg", IconStyle, "Review");
            __infobar_actionbutton_review = ActionButton("__infobar_actionbutton_review", VisibleButtonClass, __infobar_actionbutton_review_image);

            __infobar_actionbutton_container_review = Element("div", "__infobar_actionbutton_container_review", HiddenContainerClass);
            Append(__infobar_actionbutton_container_review,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_review,
                Indent8);
            return __infobar_actionbutton_container_review;
        }

        private HtmlGenericControl BuildHistory()
        {
            __infobar_actionbutton_history_image = Icon("__infobar_actionbutton_history_image", "~/images/md/icon_infobar_history.svg", IconStyle, "History");
            __infobar_actionbutton_history = ActionButton("__infobar_actionbutton_history", VisibleButtonClass, __infobar_actionbutton_history_image);

            __infobar_actionbutton_container_history = Element("div", "__infobar_actionbutton_container_history", HiddenContainerClass);
            Append(__infobar_actionbutton_container_history,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_history,
                Indent8);
            return __infobar_actionbutton_container_history;
        }

        /// <summary>
        /// Builds the button by hand with Element and Append instead of ActionButton. The result is
        /// the same div with the visible class, except that its leading whitespace has 15 spaces
        /// rather than the 16 in Indent16.
        /// </summary>
        private HtmlGenericControl BuildChangePacket()
        {
            __infobar_actionbutton_changepacket_text = Span("__infobar_actionbutton_changepacket_text", "Change Packet");
            __infobar_actionbutton_changepacket = Element("div", "__infobar_actionbutton_changepacket", VisibleButtonClass);
            Append(__infobar_actionbutton_changepacket,
                "\r\n               ",
                __infobar_actionbutton_changepacket_text,
                Indent12);

            __infobar_actionbutton_container_changepacket = Element("div", "__infobar_actionbutton_container_changepacket", HiddenContainerClass);
            Append(__infobar_actionbutton_container_changepacket,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_changepacket,
                Indent8);
            return __infobar_actionbutton_container_changepacket;
        }

        /// <summary>
        /// The filter button div is literal markup split across two strings. Its opening tag is in
        /// one string and its closing tag in the last, so the text span and bubble container placed
        /// between them render inside it, and the two strings must stay paired. Only the text span,
        /// bubble container, literal and wrapper are server controls.
        /// </summary>
        private HtmlGenericControl BuildFilter()
        {
            __infobar_actionbutton_filter_text = Span("__infobar_actionbutton_filter_text", "Filter");

            // Starts empty; setting its Text fills the bubble. By default a Literal renders its
            // Text as given, without HTML encoding.
            literal_filter_bubble_content = new Literal();
            literal_filter_bubble_content.ID = "literal_filter_bubble_content";

            // The bubble wrapper starts with its own hidden class, separate from the group's
            // hidden container class.
            __infobar_actionbutton_filter_bubblecontent_container = Element("div", "__infobar_actionbutton_filter_bubblecontent_container", "__infobar_actionbutton_bubblecontent_container_hidden");
            Append(__infobar_actionbutton_filter_bubblecontent_container,
                "\r\n                    <div class=\"__infobar_actionbutton_bubblecontent\">",
                literal_filter_bubble_content,
                "</div>" + Indent16);

            __infobar_actionbutton_container_filter = Element("div", "__infobar_actionbutton_container_filter", HiddenContainerClass);
            Append(__infobar_actionbutton_container_filter,
                Indent12, Divider(),
                Indent12 + "<div id=\"__infobar_actionbutton_filter\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_filter_text,
                Indent16, __infobar_actionbutton_filter_bubblecontent_container,
                Indent12 + "</div>" + Indent8);
            return __infobar_actionbutton_container_filter;
        }

        private HtmlGenericControl BuildSort()
        {
            // Unlike the other dividers, this one is kept in a field and given an ID, so it
            // renders as id "Img1" and can be reached from code.
            Img1 = Divider();
            Img1.ID = "Img1";

            __infobar_actionbutton_sort_text = Span("__infobar_actionbutton_sort_text", "Sort");

            literal_sort_bubble_content = new Literal();
            literal_sort_bubble_content.ID = "literal_sort_bubble_content";

            // Same bubble structure as the filter group: an empty Literal inside a literal content
            // div, wrapped in a hidden container.
            __infobar_actionbutton_sort_bubblecontent_container = Element("div", "__infobar_actionbutton_sort_bubblecontent_container", "__infobar_actionbutton_bubblecontent_container_hidden");
            Append(__infobar_actionbutton_sort_bubblecontent_container,
                "\r\n                    <div class=\"__infobar_actionbutton_bubblecontent\">",
                literal_sort_bubble_content,
                "</div>" + Indent16);

            __infobar_actionbutton_container_sort = Element("div", "__infobar_actionbutton_container_sort", HiddenContainerClass);
            // As in the filter group, the sort button div opens in one literal string and closes
            // in the last, so the text span and bubble sit inside it.
            Append(__infobar_actionbutton_container_sort,
                Indent12, Img1,
                Indent12 + "<div id=\"__infobar_actionbutton_sort\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_sort_text,
                Indent16, __infobar_actionbutton_sort_bubblecontent_container,
                Indent12 + "</div>" + Indent8);
            return __infobar_actionbutton_container_sort;
        }

        private HtmlGenericControl BuildCopy()
        {
            __infobar_actionbutton_copy_image = Icon("__infobar_actionbutton_copy_image", "~/images/md/icons/action_copy.svg", IconStyle, "Copy");
            __infobar_actionbutton_copy = ActionButton("__infobar_actionbutton_copy", VisibleButtonClass, __infobar_actionbutton_copy_image);

            __infobar_actionbutton_container_copy = Element("div", "__infobar_actionbutton_container_copy", HiddenContainerClass);
            Append(__infobar_actionbutton_container_copy,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_copy,
                Indent8);
            return __infobar_actionbutton_container_copy;
        }

        private HtmlGenericControl BuildCut()
        {
            __infobar_actionbutton_cut_image = Icon("__infobar_actionbutton_cut_image", "~/images/md/icons/action_cut.svg", IconStyle, "Cut");
            __infobar_actionbutton_cut = ActionButton("__infobar_actionbutton_cut", VisibleButtonClass, __infobar_actionbutton_cut_image);

            __infobar_actionbutton_container_cut = Element("div", "__infobar_actionbutton_container_cut", HiddenContainerClass);
            Append(__infobar_actionbutton_container_cut,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_cut,
                Indent8);
            return __infobar_actionbutton_container_cut;
        }

        private HtmlGenericControl BuildPaste()
        {
            __infobar_actionbutton_paste_image = Icon("__infobar_actionbutton_paste_image", "~/images/md/icons/action_paste.svg", IconStyle, "Paste");
            __infobar_actionbutton_paste = ActionButton("__infobar_actionbutton_paste", VisibleButtonClass, __infobar_actionbutton_paste_image);

            __infobar_actionbutton_container_paste = Element("div", "__infobar_actionbutton_container_paste", HiddenContainerClass);
            Append(__infobar_actionbutton_container_paste,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_paste,
                Indent8);
            return __infobar_actionbutton_container_paste;
        }

        /// <summary>
        /// Two literal button divs, select-all and select-none, each opened and closed around its
        /// server text span, with a divider before the first and another between them. The divs
        /// themselves are not server controls.
        /// </summary>
        private HtmlGenericControl BuildSelectAllNone()
        {
            __infobar_actionbutton_selectall_text = Span("__infobar_actionbutton_selectall_text", "Select All");
            __infobar_actionbutton_none_text = Span("__infobar_actionbutton_none_text", "None");

            __infobar_actionbutton_container_selectallnone = Element("div", "__infobar_actionbutton_container_selectallnone", HiddenContainerClass);
            Append(__infobar_actionbutton_container_selectallnone,
                Indent12, Divider(),
                Indent12 + "<div id=\"__infobar_actionbutton_selectall\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_selectall_text,
                Indent12 + "</div>" + Indent12,
                Divider(),
                Indent12 + "<div id=\"__infobar_actionbutton_selectnone\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_none_text,
                Indent12 + "</div>" + Indent8);
            return __infobar_actionbutton_container_selectallnone;
        }

        /// <summary>
        /// Text-only button with an empty label, followed by a divider, inside a hidden container.
        /// </summary>
        private HtmlGenericControl BuildItemName()
        {
            __infobar_actionbutton_itemname_text = Span("__infobar_actionbutton_itemname_text", null);
            __infobar_actionbutton_itemname = ActionButton("__infobar_actionbutton_itemname", TextOnlyButtonClass, __infobar_actionbutton_itemname_text);

            __infobar_actionbutton_container_itemname = Element("div", "__infobar_actionbutton_container_itemname", HiddenContainerClass);
            Append(__infobar_actionbutton_container_itemname,
                Indent12, __infobar_actionbutton_itemname,
                Indent12, Divider(),
                Indent8);
            return __infobar_actionbutton_container_itemname;
        }

        /// <summary>
        /// Approve and reject buttons with 20px icons. Each button is followed by a divider, so
        /// this group ends with a divider and has none before it.
        /// </summary>
        private HtmlGenericControl BuildApproveReject()
        {
            __infobar_actionbutton_approve_image = Icon("__infobar_actionbutton_approve_image", "~/images/md/icons/action_aqapprove.svg", "width:20px;padding-top:1px;", "Approve");
            __infobar_actionbutton_approve = ActionButton("__infobar_actionbutton_approve", VisibleButtonClass, __infobar_actionbutton_approve_image);

            __infobar_actionbutton_reject_image = Icon("__infobar_actionbutton_reject_image", "~/images/md/icons/action_aqreject.svg", "width:20px;padding-top:1px;", "Reject");
            __infobar_actionbutton_reject = ActionButton("__infobar_actionbutton_reject", VisibleButtonClass, __infobar_actionbutton_reject_image);

            __infobar_actionbutton_container_approvereject = Element("div", "__infobar_actionbutton_container_approvereject", HiddenContainerClass);
            Append(__infobar_actionbutton_container_approvereject,
                Indent12, __infobar_actionbutton_approve,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_reject,
                Indent12, Divider(),
                Indent8);
            return __infobar_actionbutton_container_approvereject;
        }

        /// <summary>
        /// The position label starts as "Item 1 of 1" inside a literal text-only div. After it come
        /// a divider, the previous button, a divider and the next button.
        /// </summary>
        private HtmlGenericControl BuildPrevNext()
        {
            __infobar_actionbutton_position_text = Span("__infobar_actionbutton_position_text", "Item 1 of 1");

            __infobar_actionbutton_previous_text = Span("__infobar_actionbutton_previous_text", "Previous");
            __infobar_actionbutton_previous = ActionButton("__infobar_actionbutton_previous", VisibleButtonClass, __infobar_actionbutton_previous_text);

            __infobar_actionbutton_next_text = Span("__infobar_actionbutton_next_text", "Next");
            __infobar_actionbutton_next = ActionButton("__infobar_actionbutton_next", VisibleButtonClass, __infobar_actionbutton_next_text);

            __infobar_actionbutton_container_prevnext = Element("div", "__infobar_actionbutton_container_prevnext", HiddenContainerClass);
            // The position div opens in this string and closes in the next one; its text span is
            // the only server control inside it.
            Append(__infobar_actionbutton_container_prevnext,
                Indent12 + "<div id=\"__infobar_actionbutton_position\" class=\"__infobar_actionbutton_textonly\">" + Indent16,
                __infobar_actionbutton_position_text,
                Indent12 + "</div>" + Indent12,
                Divider(),
                Indent12, __infobar_actionbutton_previous,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_next,
                Indent8);
            return __infobar_actionbutton_container_prevnext;
        }

        /// <summary>
        /// Three view switches whose wrapper divs are literal markup, so only the images are server
        /// controls. The card view div starts with the hidden button class and the list and minimal
        /// view divs with the visible class.
        /// </summary>
        private HtmlGenericControl BuildChangeView()
        {
            __infobar_actionbutton_cardview_image = Icon("__infobar_actionbutton_cardview_image", "~/images/md/icon_infobar_cardview.png", "padding-top:1px;", "Card View");
            __infobar_actionbutton_listview_image = Icon("__infobar_actionbutton_listview_image", "~/images/md/icon_infobar_listview.png", "padding-top:1px;", "List View");
            __infobar_actionbutton_minimalview_image = Icon("__infobar_actionbutton_minimalview_image", "~/images/md/icon_infobar_minimalview.png", "padding-top:1px;", "Minimal View");

            __infobar_actionbutton_container_changeview = Element("div", "__infobar_actionbutton_container_changeview", HiddenContainerClass);
            Append(__infobar_actionbutton_container_changeview,
                Indent12, Divider(),
                Indent12 + "<div id=\"__infobar_actionbutton_cardview\" class=\"__infobar_actionbutton_hidden\">" + Indent16,
                __infobar_actionbutton_cardview_image,
                Indent12 + "</div>" + Indent12 + "<div id=\"__infobar_actionbutton_listview\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_listview_image,
                Indent12 + "</div>" + Indent12 + "<div id=\"__infobar_actionbutton_minimalview\" class=\"__infobar_actionbutton_visible\">" + Indent16,
                __infobar_actionbutton_minimalview_image,
                Indent12 + "</div>" + Indent8);
            return __infobar_actionbutton_container_changeview;
        }

        /// <summary>
        /// Both buttons start with the hidden button class inside a hidden container. To show
        /// either one, both the container's class and that button's own class must change.
        /// </summary>
        private HtmlGenericControl BuildExportResultsOrDownload()
        {
            __infobar_actionbutton_exportresults_image = Icon("__infobar_actionbutton_exportresults_image", "~/images/md/icon_infobar_exportresults.png", "padding-top:1px;", "Export Results");
            __infobar_actionbutton_exportresults = ActionButton("__infobar_actionbutton_exportresults", HiddenButtonClass, __infobar_actionbutton_exportresults_image);

            // The download icon adds a fixed 17px height to its style; the export icon only sets
            // padding.
            __infobar_actionbutton_download_image = Icon("__infobar_actionbutton_download_image", "~/images/md/icons/action_download.svg", "padding-top:1px;height:17px;", "Download");
            __infobar_actionbutton_download = ActionButton("__infobar_actionbutton_download", HiddenButtonClass, __infobar_actionbutton_download_image);

            __infobar_actionbutton_container_exportresults_or_download = Element("div", "__infobar_actionbutton_container_exportresults_or_download", HiddenContainerClass);
            Append(__infobar_actionbutton_container_exportresults_or_download,
                Indent12, Divider(),
                Indent12, __infobar_actionbutton_exportresults,
                Indent12, __infobar_actionbutton_download,
                Indent8);
            return __infobar_actionbutton_container_exportresults_or_download;
        }

        /// <summary>
        /// Built directly rather than with Element so that it can also get an inline margin. As
        /// built it holds only whitespace, so anything it shows must be added later.
        /// </summary>
        private HtmlGenericControl BuildRightSideText()
        {
            __infobar_rightsidetext = new HtmlGenericControl("div");
            __infobar_rightsidetext.ID = "__infobar_rightsidetext";
            __infobar_rightsidetext.Attributes["style"] = "margin:4px 8px 0 0";
            __infobar_rightsidetext.Attributes["class"] = HiddenContainerClass;
            Append(__infobar_rightsidetext, Indent8);
            return __infobar_rightsidetext;
        }

        /// <summary>
        /// Turns each string part into a LiteralControl and passes any other part through
        /// unchanged. It adds them through IParserAccessor.AddParsedSubObject, the same route the
        /// page parser takes, so parts are appended in argument order. An empty string still
        /// becomes an empty LiteralControl.
        /// </summary>
        private static void Append(Control parent, params object[] parts)
        {
            IParserAccessor accessor = parent;
            foreach (object part in parts)
            {
                string text = part as string;
                accessor.AddParsedSubObject(text != null ? new LiteralControl(text) : part);
            }
        }

        /// <summary>
        /// A null cssClass leaves out the class attribute entirely rather than writing an empty
        /// one. The ID is assigned in every case, including null.
        /// </summary>
        private static HtmlGenericControl Element(string tag, string id, string cssClass)
        {
            HtmlGenericControl element = new HtmlGenericControl(tag);
            element.ID = id;
            if (cssClass != null)
            {
                element.Attributes["class"] = cssClass;
            }
            return element;
        }

        /// <summary>
        /// A null text yields an empty span, which is used for labels and numbers filled later. Any
        /// other text becomes a single LiteralControl child.
        /// </summary>
        private static HtmlGenericControl Span(string id, string text)
        {
            HtmlGenericControl span = Element("span", id, null);
            if (text != null)
            {
                Append(span, text);
            }
            return span;
        }

        /// <summary>
        /// Wraps the content between Indent16 and Indent12 so the generated markup nests like the
        /// hand-written parts. For example, ActionButton("x", VisibleButtonClass, icon) renders a
        /// div with id x, the visible class and the icon as its only control.
        /// </summary>
        private static HtmlGenericControl ActionButton(string id, string cssClass, Control content)
        {
            HtmlGenericControl button = Element("div", id, cssClass);
            Append(button, Indent16, content, Indent12);
            return button;
        }

        /// <summary>
        /// Returns a new image on every call so that each slot gets its own control. HtmlImage
        /// resolves the "~/" source to an application-rooted URL when it renders. The empty alt
        /// marks the image as decorative in HTML.
        /// </summary>
        private static HtmlImage Divider()
        {
            HtmlImage image = new HtmlImage();
            image.Attributes["class"] = "__infobar_divider";
            image.Src = "~/images/md/infobar_divider.png";
            image.Alt = "";
            return image;
        }

        /// <summary>
        /// The title goes into both alt and the title attribute, so the same text serves as the
        /// hover tooltip and the fallback text. The style string is written as given.
        /// </summary>
        private static HtmlImage Icon(string id, string source, string style, string title)
        {
            HtmlImage image = new HtmlImage();
            image.ID = id;
            image.Src = source;
            image.Attributes["style"] = style;
            image.Alt = title;
            image.Attributes["title"] = title;
            return image;
        }
    }
}
