/*
 * Pages content cards: select a page number, then fetch that page's card HTML.
 */
using System.Web.UI;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public interface IContentCardCollection
    {
        void SetCurrentPage(int pageNumber);
        string GetContentCardHtmlForCurrentPage();
    }
}
