using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using Dravobex.NetExt;
using dtSearch.Engine;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public class ViewQCard : SecurityBasePage
	{
		private User currentUser;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			currentUser = myUtil.GetCurrentUser(this);

			bool isPacket = false;
			List<string> queryStringFiles = new List<string>();

			if (Request.QueryString["packet"] != null)
			{
				isPacket = true;
				for (int i = 0; Request.QueryString["id" + i.ToString()] != null; i++)
				{
					queryStringFiles.Add(Request.QueryString["id" + i.ToString()]);
				}
			}

			// setup a QCard object and see if the QCard is in the database
			QCard qcard = new QCard();
			string qcardId = "";
			if (!isPacket)
			{
				if (Request.QueryString["id"] == null)
				{
					return;
				}
				else
				{
					qcardId = Request.QueryString["id"];
					// see if the QCard_Id(a key from the data base)
					// was in the URL and fetch the path and lookup fileds
					// from the database
					if (qcard.LoadCustom(qcardId) == false)
					{
						return;
					}
				}
			}

			// if the QCard is to be placed at the end of the doc (EndOfDoc)
			// bool is set
			bool isEod = false;
			if (Request.QueryString["eod"] != null)
			{
				if (Request.QueryString["eod"] == "1")
				{
					isEod = true;
				}
			}

			using (MemoryStream ms = new MemoryStream())
			{
				QCardPdf q = new QCardPdf();

				if (isPacket == true)
				{
					q.CreateQCardPacketPdf(queryStringFiles, ms, isEod ? QCardReserved.Stop : (QCardReserved?)null, currentUser.UserOptions.AutoPrintQCardEnum);
				}
				else
				{
					q.CreateQCardPdf(qcard, ms, isEod ? QCardReserved.Stop : (QCardReserved?)null, currentUser.UserOptions.AutoPrintQCardEnum);
				}

				ms.Seek(0, System.IO.SeekOrigin.Begin);

				Response.Clear();
				Response.ClearHeaders();
				Response.Expires = -1;
				Response.ContentType = "Application/pdf";
				Response.AppendHeader("Accept-Ranges", "none");
				Response.AppendHeader("Accept-Header",
									  ms.Length.ToString("D"));
				Response.AppendHeader("Content-Disposition", "inline;filename=\"QCard.pdf\"");
				Response.AppendHeader("Content-Length", ms.Length.ToString("D"));

				using (BinaryWriter writer = new BinaryWriter(Response.OutputStream) )
				{
					writer.Write(ms.ToArray() );
					writer.Flush();
					writer.Close();
				}

				ms.Close();
			}

			Response.Flush();
			Response.End();
		}

		protected override void SetDefaultFramesetUrl()
		{
			_defaultFrameSetUrl = "";
		}
	}
}
