/*
 * Wraps a ContentCard control and exposes it through InnerUserControl. The data sources load this
 * wrapper by its ascx path to create their cards.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers
{
	public class ContentCardWrapper : MaterialDesignUserControlWrapper
	{
        protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCard InnerContentCard;

        // Properties
        public override UserControl InnerUserControl => InnerContentCard;
	}
}
