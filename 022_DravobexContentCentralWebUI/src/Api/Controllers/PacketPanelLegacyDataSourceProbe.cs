/*
 * Subclasses the packet content-card data source only to read its protected sort order and column
 * filters from outside the class.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Exposes the packet data source's sort order and column filters.
    /// </summary>
    internal sealed class PacketPanelLegacyDataSourceProbe : ContentCardCollectionPacketDataSource
    {
        /// <summary>
        /// Forwards the page, user, packet, session and search flag, and passes false and null for
        /// the remaining base constructor parameters.
        /// </summary>
        public PacketPanelLegacyDataSourceProbe(
            Page page,
            User currentUser,
            Packet packet,
            HttpSessionState sessionState,
            bool isPacketSearch)
            : base(page, currentUser, packet, sessionState, isPacketSearch, false, null, null, null)
        {
        }

        /// <summary>
        /// Both properties return the base class's _dataOrder and _filters fields as they stand
        /// when read.
        /// </summary>
        public LocalContentCardCollectionDataSource.DataOrder DataOrder => _dataOrder;
        public ColumnFilters2 Filters => _filters;
    }
}
