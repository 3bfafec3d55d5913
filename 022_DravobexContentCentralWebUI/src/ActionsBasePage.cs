/*
 * A page base that inherits the security page behaviour and changes only the default frameset URL,
 * which it leaves blank.
 */
namespace Dravobex.ContentCentral.WebUI
{
	using System.Web;
	using System.Web.Caching;
	using System.Web.Configuration;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	public class ActionsBasePage : SecurityBasePage
	{
        public ActionsBasePage()
            : base()
        {

        }

	    #region Overridden Methods
	    protected override void SetDefaultFramesetUrl()
        {
            // This assigns an empty value, whereas the capture page base assigns an application
            // path.
            _defaultFrameSetUrl = "";
        }
        #endregion
    }
}
