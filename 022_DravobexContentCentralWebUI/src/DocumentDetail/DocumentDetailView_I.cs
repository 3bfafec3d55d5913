/*
 * Builds the document detail page. Controls go to the left primary or secondary area, script goes
 * to the left side's initial scripts, and named content goes to the right packet tab, whose pager
 * can be enabled. Hidden packet document and template ids are set here as well.
 */
using System;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    public interface DocumentDetailView_I : IViewBase
    {
        void AddControlToDetailLeftPrimaryContent(Control control);
        void AddControlToDetailLeftSecondaryContent(Control control);

        void AddDetailLeftScriptContentToInitialScriptsContainer(string scriptContent);
        void AddContentToDetailRightPacketTab(string content, string itemName);
        void EnablePacketTabContentPager();
        void SetHiddenPacketDocumentId(Guid docId);
        void SetHiddenPacketTemplateId(Guid packetTemplateId);
        /// <summary>
        /// The data source and its selected value arrive together in one call.
        /// </summary>
        void SetPacketTemplateDataSource(IOnDemandComboBoxDataSource dataSource, OnDemandComboBoxValue selectedValue);

		void AddDocPropTabMouseDownScriptContent(string scriptContent);
		string DownloadAttachmentsUrl { set; }
    }
}
