namespace Dravobex.ASPNET.Controls.MaterialDesign.Components {
    
    
    public partial class InfoBar {
        
        /// <summary>
        /// __infobar_primaryinfo control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo;
        
        /// <summary>
        /// __infobar_primaryinfo_version control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden __infobar_primaryinfo_version;
        
        /// <summary>
        /// __infobar_primaryinfo_v1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v1;
        
        /// <summary>
        /// __infobar_primaryinfo_numbertotal control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_numbertotal;
        
        /// <summary>
        /// __infobar_primaryinfo_numbertotal_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_numbertotal_text;
        
        /// <summary>
        /// __infobar_primaryinfo_numbervisible control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_numbervisible;
        
        /// <summary>
        /// __infobar_primaryinfo_numbervisible_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_numbervisible_text;
        
        /// <summary>
        /// __infobar_primaryinfo_v2 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_foldersvisible control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_foldersvisible;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_foldersfractionseparator control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_foldersfractionseparator;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_folderstotal_number control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_folderstotal_number;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_folderstotal_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_folderstotal_text;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_filesvisible control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_filesvisible;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_filesfractionseparator control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_filesfractionseparator;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_filestotal_number control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_filestotal_number;
        
        /// <summary>
        /// __infobar_primaryinfo_v2_filestotal_number_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryinfo_v2_filestotal_number_text;
        
        /// <summary>
        /// __infobar_secondaryinfo_numberselected_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_secondaryinfo_numberselected_text;
        
        /// <summary>
        /// __infobar_primaryactions_container_pdfstreaming control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_primaryactions_container_pdfstreaming;
        
        /// <summary>
        /// __infobar_previous5 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_previous5;
        
        /// <summary>
        /// __infobar_previous5_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_previous5_text;
        
        /// <summary>
        /// __infobar_previouspage control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_previouspage;
        
        /// <summary>
        /// __infobar_previouspage_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_previouspage_text;
        
        /// <summary>
        /// __infobar_nextpage control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_nextpage;
        
        /// <summary>
        /// __infobar_nextpage_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_nextpage_text;
        
        /// <summary>
        /// __infobar_next5 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_next5;
        
        /// <summary>
        /// __infobar_next5_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_next5_text;
        
        /// <summary>
        /// __infobar_range control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_range;
        
        /// <summary>
        /// __infobar_range_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_range_text;
        
        /// <summary>
        /// __infobar_original control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_original;
        
        /// <summary>
        /// __infobar_original_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_original_text;
        
        /// <summary>
        /// __infobar_container_leftsidetextwithdivider control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_container_leftsidetextwithdivider;
        
        /// <summary>
        /// __infobar_actionbutton_leftsidetextwithdivider control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_leftsidetextwithdivider;
        
        /// <summary>
        /// __infobar_actionbutton_leftsidetextwithdivider_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_leftsidetextwithdivider_text;
        
        /// <summary>
        /// __infobar_actionbutton_container_signatures_awaiting control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_signatures_awaiting;
        
        /// <summary>
        /// __infobar_actionbutton_signatures_awaiting control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_signatures_awaiting;
        
        /// <summary>
        /// __infobar_actionbutton_signatures_awaiting_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_signatures_awaiting_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_admin control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_admin;
        
        /// <summary>
        /// __infobar_actionbutton_admin control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_admin;
        
        /// <summary>
        /// __infobar_actionbutton_admin_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_admin_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_review control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_review;
        
        /// <summary>
        /// __infobar_actionbutton_review control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_review;
        
        /// <summary>
        /// __infobar_actionbutton_review_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_review_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_history control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_history;
        
        /// <summary>
        /// __infobar_actionbutton_history control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_history;
        
        /// <summary>
        /// __infobar_actionbutton_history_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_history_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_changepacket control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_changepacket;
        
        /// <summary>
        /// __infobar_actionbutton_changepacket control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_changepacket;
        
        /// <summary>
        /// __infobar_actionbutton_changepacket_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_changepacket_text;
        
        /// <summary>
        /// __infobar_actionbutton_container_filter control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_filter;
        
        /// <summary>
        /// __infobar_actionbutton_filter_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_filter_text;
        
        /// <summary>
        /// __infobar_actionbutton_filter_bubblecontent_container control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_filter_bubblecontent_container;
        
        /// <summary>
        /// literal_filter_bubble_content control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Literal literal_filter_bubble_content;
        
        /// <summary>
        /// __infobar_actionbutton_container_sort control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_sort;
        
        /// <summary>
        /// Img1 control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage Img1;
        
        /// <summary>
        /// __infobar_actionbutton_sort_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_sort_text;
        
        /// <summary>
        /// __infobar_actionbutton_sort_bubblecontent_container control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_sort_bubblecontent_container;
        
        /// <summary>
        /// literal_sort_bubble_content control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Literal literal_sort_bubble_content;
        
        /// <summary>
        /// __infobar_actionbutton_container_copy control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_copy;
        
        /// <summary>
        /// __infobar_actionbutton_copy control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_copy;
        
        /// <summary>
        /// __infobar_actionbutton_copy_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_copy_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_cut control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_cut;
        
        /// <summary>
        /// __infobar_actionbutton_cut control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_cut;
        
        /// <summary>
        /// __infobar_actionbutton_cut_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_cut_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_paste control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_paste;
        
        /// <summary>
        /// __infobar_actionbutton_paste control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_paste;
        
        /// <summary>
        /// __infobar_actionbutton_paste_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_paste_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_selectallnone control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_selectallnone;
        
        /// <summary>
        /// __infobar_actionbutton_selectall_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_selectall_text;
        
        /// <summary>
        /// __infobar_actionbutton_none_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_none_text;
        
        /// <summary>
        /// __infobar_actionbutton_container_itemname control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_itemname;
        
        /// <summary>
        /// __infobar_actionbutton_itemname control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_itemname;
        
        /// <summary>
        /// __infobar_actionbutton_itemname_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_itemname_text;
        
        /// <summary>
        /// __infobar_actionbutton_container_approvereject control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_approvereject;
        
        /// <summary>
        /// __infobar_actionbutton_approve control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_approve;
        
        /// <summary>
        /// __infobar_actionbutton_approve_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_approve_image;
        
        /// <summary>
        /// __infobar_actionbutton_reject control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_reject;
        
        /// <summary>
        /// __infobar_actionbutton_reject_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_reject_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_prevnext control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_prevnext;
        
        /// <summary>
        /// __infobar_actionbutton_position_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_position_text;
        
        /// <summary>
        /// __infobar_actionbutton_previous control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_previous;
        
        /// <summary>
        /// __infobar_actionbutton_previous_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_previous_text;
        
        /// <summary>
        /// __infobar_actionbutton_next control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_next;
        
        /// <summary>
        /// __infobar_actionbutton_next_text control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_next_text;
        
        /// <summary>
        /// __infobar_actionbutton_container_changeview control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_changeview;
        
        /// <summary>
        /// __infobar_actionbutton_cardview_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_cardview_image;
        
        /// <summary>
        /// __infobar_actionbutton_listview_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_listview_image;
        
        /// <summary>
        /// __infobar_actionbutton_minimalview_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_minimalview_image;
        
        /// <summary>
        /// __infobar_actionbutton_container_exportresults_or_download control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_container_exportresults_or_download;
        
        /// <summary>
        /// __infobar_actionbutton_exportresults control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_exportresults;
        
        /// <summary>
        /// __infobar_actionbutton_exportresults_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_exportresults_image;
        
        /// <summary>
        /// __infobar_actionbutton_download control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_actionbutton_download;
        
        /// <summary>
        /// __infobar_actionbutton_download_image control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlImage __infobar_actionbutton_download_image;
        
        /// <summary>
        /// __infobar_rightsidetext control.
        /// </summary>
        /// <remarks>
        /// Auto-generated field.
        /// To modify move field declaration from designer file to code-behind file.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl __infobar_rightsidetext;
    }
}
