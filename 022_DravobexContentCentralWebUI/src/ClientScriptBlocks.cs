namespace Dravobex.ContentCentral.WebUI
{
	using System.Web.UI;
	using System.Web.UI.HtmlControls;

	/// <summary>
	/// Builds inline script blocks and registers them with the page's ClientScriptManager.
	/// </summary>
	public class ClientScriptBlocks
	{
		public FrameScriptBlocks FrameScripts = new FrameScriptBlocks();

		#region Constructors
		public ClientScriptBlocks()
		{
		}
		#endregion

        #region ReplaceLocationOnLoad

		/// <summary>
		/// Sets the client to replace the location with the given URL on Load.
		/// </summary>
		/// <param name="currentPage"></param>
		/// <param name="clientUrl"></param> 
        public void ReplaceLocationOnLoad(Page currentPage, string clientUrl)
        {
			System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();

			// clientUrl goes as-is into a single-quoted script literal, so it must not contain
			// quotes or line breaks.
			strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
			strScriptBlock.Append("<!--\r\n");
			// replace() leaves no history entry, so Back skips this page.
			strScriptBlock.Append("	window.location.replace('" + clientUrl + "')\r\n");
			strScriptBlock.Append("// -->\r\n");
			strScriptBlock.Append("</script>");

            // This and UpdateLocationOnLoad share the key "UpdateLocation". Only the first one
            // registered in a request is emitted.
            currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "UpdateLocation", strScriptBlock.ToString());
        }
        #endregion

        #region UpdateLocationOnLoad

		/// <summary>
		/// Sets the client to change the location with the given URL onLoad(0
		/// </summary>
		/// <param name="currentPage"></param>
		/// <param name="clientUrl"></param> 
        public void UpdateLocationOnLoad(Page currentPage, string clientUrl)
        {
			System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
			strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
			strScriptBlock.Append("<!--\r\n");
			// Setting href adds a history entry, unlike ReplaceLocationOnLoad.
			strScriptBlock.Append("	window.location.href = '" + clientUrl + "'\r\n");
			strScriptBlock.Append("// -->\r\n");
			strScriptBlock.Append("</script>");
			
			currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "UpdateLocation", strScriptBlock.ToString());

			return;
        }

        #endregion

        #region SetFocus

		/// <summary>
		/// Sets the Focus inside the client  given HTML page to the given control
		/// </summary>
		/// <param name="control"></param>
		public void SetFocus(Control control)
		{
			// Do not move this to OnPreRender. This page seems to re-render under some circumstances and even though the 
			// control keeps focus, the browser wipes it out, so don't move it to a later event.
			System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
			strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
			strScriptBlock.Append("<!--\r\n");
			strScriptBlock.Append("	try {\r\n");
			strScriptBlock.Append("		document.");

            // must be in a form tag
            Control parent = control.Parent;
            // Walks up to the enclosing HtmlForm; the control must sit inside a server form.
            while (! (parent is HtmlForm))
            {
                parent = parent.Parent;
            }

			//form
			strScriptBlock.Append(parent.ClientID);

			//['control']
			strScriptBlock.Append("['"); 
			// UniqueID is the rendered name attribute used to index the form's elements.
			strScriptBlock.Append(control.UniqueID);
			strScriptBlock.Append("'].focus();\r\n");
			strScriptBlock.Append("	}\r\n");
			strScriptBlock.Append("	catch(ex) {}\r\n");
			strScriptBlock.Append("// -->\r\n");
			strScriptBlock.Append("</script>\r\n");

			// The try/catch in the script keeps a missing or hidden element from raising a browser
			// error.
			control.Page.ClientScript.RegisterStartupScript(control.Page.GetType(), "SetFocus", strScriptBlock.ToString());

			return;
		}

        #endregion

        public class FrameScriptBlocks
		{
			public FrameScriptBlocks()
			{
			}

        #region InitFramesOnLoad

			/// <summary>
			/// Places all possible frames under client control in a known initialized state
			/// </summary>
			/// <param name="currentPage"></param>
			public void InitFramesOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script defer='defer' language='javascript' type='text/javascript'>\r\n");
				strScriptBlock.Append("<!--\r\n");
				// Depends on window.ccTop, which comes from the ccTop.js script that BasePage
				// adds.
				strScriptBlock.Append("	window.ccTop.InitFrames();");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "InitFrames", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region ReplaceFrameLocationOnLoad

			/// <summary>
			/// Replaces the location of the given frame with the given URL onLoad()
			/// </summary>
			/// <param name="currentPage"></param>
			/// <param name="frame"></param>
			/// <param name="clientUrl"></param> 
			public void ReplaceFrameLocationOnLoad(Page currentPage, string frame, string clientUrl)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer='defer'>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.open('" + clientUrl + "', '" + frame + "');\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>");
			
				// The key includes the frame name, so several frames can be redirected in one
				// request.
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "UpdateFrameLoc_" + frame, strScriptBlock.ToString());

				return;
			}
			#endregion

        #region MakeFrames

			/// <summary>
			/// Puts the current client window into a frameset. Note: Unlike the MakeFrame method in the ContentCentral.js client implementation,
			/// this creates the full frameset. The ContentCentral.js client implementation adds an addition frame to the existing one.
			/// </summary>
			public void MakeFrames(Page currentPage, string framesetClientUrl)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript'>\r\n");
				strScriptBlock.Append("<!--\r\n");
				// Only a top-level window is sent to the frameset; a page already inside frames is
				// left alone.
				strScriptBlock.Append("	if(top == self) {\r\n");
				strScriptBlock.Append("		window.top.location.href = '" + framesetClientUrl + "'\r\n");
				strScriptBlock.Append("	}\r\n	else {}\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				// A client script block renders at the start of the form and runs at once, before
				// the page body loads.
				currentPage.ClientScript.RegisterClientScriptBlock(currentPage.GetType(), "MakeFrames", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region BreakFrames

			/// <summary>
			/// Sets the client window to come out of any frames this window is in.
			/// </summary>
			public void BreakFrames(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript'>\r\n");
				strScriptBlock.Append("<!--\r\n");
				// A window with any parent frames reloads itself as the top window.
				strScriptBlock.Append("	if(parent.frames.length != 0) {\r\n");
				strScriptBlock.Append("		window.top.location.href = self.location.href\r\n");
				strScriptBlock.Append("	}\r\n	else {}\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterClientScriptBlock(currentPage.GetType(), "BreakFrames", strScriptBlock.ToString());

				return;
			}

        #endregion

        #region BreakContentCentralFrames

			/// <summary>
			/// Sets the client window to come out the ContentCentral.js frames this window is in.
			/// </summary>
			public void BreakContentCentralFrames(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript'>\r\n");
				strScriptBlock.Append("<!--\r\n");
				// Only leaves the application's own frame root, not frames of an outer host page.
				strScriptBlock.Append("	if(window != window.ccTop) {\r\n");
				strScriptBlock.Append("		window.ccTop.location.href = self.location.href\r\n");
				strScriptBlock.Append("	}\r\n	else {}\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterClientScriptBlock(currentPage.GetType(), "BreakContentCentralFrames", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region ShowLeftOnLoad

			/// <summary>
			/// Shows the Left (main navigation) frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void ShowLeftOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				// Each show/hide method uses its own key, so a show and a hide can both be
				// registered in one request.
				strScriptBlock.Append("ccMenuFrame"); //LEFT_FRAME
				strScriptBlock.Append(".fs5_showLeftFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_showLeftFrame", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region HideLeftOnLoad

			/// <summary>
			/// Hides the Left (main navigation) frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void HideLeftOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				strScriptBlock.Append("ccMenuFrame"); //LEFT_FRAME
				strScriptBlock.Append(".fs5_hideLeftFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_hideLeftFrame", strScriptBlock.ToString());

				return;
			}

        #endregion

        #region ShowRightOnLoad

			/// <summary>
			/// Shows the Right frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void ShowRightOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				strScriptBlock.Append("ccMenuFrame"); //RIGHT_FRAME
				strScriptBlock.Append(".fs5_showRightFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_showRightFrame", strScriptBlock.ToString());

				return;
			}

        #endregion

        #region HideRightOnLoad

			/// <summary>
			/// Hides the Right frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void HideRightOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				strScriptBlock.Append("ccMenuFrame"); //RIGHT_FRAME
				strScriptBlock.Append(".fs5_hideRightFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_hideRightFrame", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region ShowLowerOnLoad

			/// <summary>
			/// Shows the Lower frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void ShowLowerOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				strScriptBlock.Append("ccMenuFrame"); //LOWER_FRAME
				strScriptBlock.Append(".fs5_showLowerFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_showLowerFrame", strScriptBlock.ToString());

				return;
			}
        #endregion

        #region HideLowerOnLoad

			/// <summary>
			/// Hides the Lower frame of the ContentCentral client application.
			/// </summary>
			/// <param name="currentPage"></param>
			public void HideLowerOnLoad(Page currentPage)
			{
				System.Text.StringBuilder strScriptBlock = new System.Text.StringBuilder();
			
				strScriptBlock.Append("\r\n<script language='JavaScript' type='text/javascript' defer>\r\n");
				strScriptBlock.Append("<!--\r\n");
				strScriptBlock.Append("	window.ccTop.");
				strScriptBlock.Append("ccMenuFrame"); //LOWER_FRAME
				strScriptBlock.Append(".fs5_hideLowerFrame()\r\n");
				strScriptBlock.Append("// -->\r\n");
				strScriptBlock.Append("</script>\r\n");
			
				currentPage.ClientScript.RegisterStartupScript(currentPage.GetType(), "fs5_hideLowerFrame", strScriptBlock.ToString());

				return;
			}
			#endregion
		}
	}
}
