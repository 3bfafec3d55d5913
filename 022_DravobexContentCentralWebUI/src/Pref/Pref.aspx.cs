using System;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Pref {
	/// <summary>
	/// Preferences root page; it answers with no cache expiry set and registers the search provider
	/// before the base load runs.
	/// </summary>
	public class Pref : PrefBasePage {
		protected Localize locNoFrames;
		
		protected override void OnLoad(EventArgs e) {
			//Setting the Expires property of the Response object to -1 prevents
			//ASP.NET from setting the Expires information in the HTTP Headers.
			Response.Expires = -1;
			myUtil.AddOpenSearchProvider( this );
			base.OnLoad (e);
		} // end OnLoad()

		/// <summary>
		/// Left empty on purpose: as the root, this page keeps its session parameters for the pages
		/// below it.
		/// </summary>
		public override void RemoveSessionParms () {
			// do nothing, this page is the root and should never remove its parms
		} // end RemoveSessionParms()
	} // end class
} // end namespace
