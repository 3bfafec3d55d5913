/*
 * Renders one page of content cards from a data source into an HTML string. The cards are followed
 * by script calls that update the info bar counts and hide the pager after the last page. Set
 * DataSource, the page size (through the constructor) and the page number before rendering. Each
 * card passes through an optional pre-render handler, and the list of rendered cards goes to a
 * callback at the end.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentCardCollection : MaterialDesignUserControl, IContentCardCollection
    {
        public ContentCardCollectionDataSource DataSource { get; set; }

        private int _pageNumber { get; set; }
        private int _pageSize { get; set; }

        public Action<ContentCard> ContentCardPreRenderHandler { private get; set; }
        public Action<List<ContentCard>> OnContentCardsRendered { get; set; }

        #region Constructors

        public ContentCardCollection()
            : base()
        {
        }

        public ContentCardCollection(int pageSize)
            : base()
        {
            // Page sizes below 1 become 1; the parameterless constructor leaves the size at 0.
            _pageSize = (pageSize > 0 ? pageSize : 1);
        }

        #endregion Constructors

        #region Public Methods

        public void SetCurrentPage(int pageNumber)
        {
            // Negative page numbers are clamped to 0, so the first page is always 0.
            _pageNumber = (pageNumber >= 0 ? pageNumber : 0);
        }

        // The client metadata is performed here because of the need to perform a loop
        public string GetContentCardHtmlForCurrentPage()
        {
            using (HtmlTextWriter htmlWriter = new HtmlTextWriter(new System.IO.StringWriter()))
            {
                ContentCardCollectionDataSource.CountInfo count;

                // The data source fills count with the document and folder numbers used in the
                // scripts below.
                var contentCards = DataSource.GetContentCardsByPage(_pageNumber, _pageSize, out count);
                var contentCardPreRenderHandler = this.ContentCardPreRenderHandler;

                List<ContentCard> renderedCards = new List<ContentCard>();

                foreach (var folder in contentCards)
                {
                    //Client metadata
                    if (contentCardPreRenderHandler != null)
                    {
                        // Runs before rendering, so the handler can still change the card, e.g. by
                        // adding client metadata.
                        contentCardPreRenderHandler(folder);
                    }

                    folder.RenderControl(htmlWriter);
                    renderedCards.Add(folder);
                }

                // The callback gets the cards in render order after all of them are written. In
                // the scripts that follow, page 0 with 12 documents and 3 folders emits
                // infobar_primaryinfo_numbervisible_set(12,3). Later pages emit the _add variant,
                // so the counts accumulate.
                if (OnContentCardsRendered != null)
                {
                    OnContentCardsRendered(renderedCards);
                }

                //Actions to be performed after the page load
                if (_pageNumber == 0)
                {
                    //Set infobar primaryinfo numbers
                    HtmlHelper.RenderScriptElement(htmlWriter, "infobar_primaryinfo_numbervisible_set(" + count.Documents.ToString() + "," + count.Folders.ToString() + ");");
                }
                else if (_pageNumber > 0)
                {
                    //Add infobar primaryinfo numbers
                    HtmlHelper.RenderScriptElement(htmlWriter, "infobar_primaryinfo_numbervisible_add(" + count.Documents.ToString() + "," + count.Folders.ToString() + ");");
                }
                // Checked on every page, so a first page that already holds all the data both sets
                // the counts and hides the pager.
                if (DataSource.PageIsEndOfData(_pageNumber, _pageSize))
                {
                    HtmlHelper.RenderScriptElement(htmlWriter, "contentpager_hide();");
                }

                return htmlWriter.InnerWriter.ToString().Trim();
            }
        }

        #endregion Public Methods

        /// <summary>
        /// Each call of Render or GetContentCardHtmlForCurrentPage queries the data source again.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(GetContentCardHtmlForCurrentPage());
        }

    }
}
