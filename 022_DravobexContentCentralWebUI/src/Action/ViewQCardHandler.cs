/*
 * Produces a PDF of one QCard, or of a packet of QCards, and writes it inline to the response. The
 * query string selects the mode: a packet with numbered ids, or a single id that must load. The
 * PDF is built in memory using the current user's auto-print option and an optional reserved value
 * for extract on demand. It is then sent with its length and with caching disabled.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Renders one QCard or a packet of QCards as a PDF.
    /// </summary>
    public class ViewQCardHandler : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// True lets ASP.NET reuse one instance across requests; this handler keeps only local
        /// variables.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {

            // The user is read from the session up front because its auto-print option goes to the
            // PDF builder in both modes.
            User user = new Utility().GetCurrentUser(context.Session);

            bool isPacket = false;

            List<string> idList = new List<string>();

            if(context.Request.QueryString["packet"] != null)
            {
                isPacket = true;
                int index = 0;

                // Ids are read as id0, id1, id2 and so on, stopping at the first missing index.
                // For example, id0, id1 and id3 yield only id0 and id1, and a missing id0 yields
                // an empty list.
                while(context.Request.QueryString["id" + index.ToString()] != null)
                {
                    idList.Add(context.Request.QueryString["id" + index.ToString()]);
                    index = index + 1;
                }
            }

            QCard qCard = new QCard();

            string id = "";

            if (!isPacket)
            {
                // In single mode, a missing id or one that fails to load ends the request without
                // writing a body.
                if (context.Request.QueryString["id"] == null)
                {
                    return;
                }

                id = context.Request.QueryString["id"];

                if (!qCard.LoadCustom(id))
                {
                    return;
                }
            }

            bool extractOnDemand = false;

            // Only the exact value 1 turns on extract on demand, which passes QCardReserved.Stop
            // to the PDF builder instead of null.
            if (context.Request.QueryString["eod"] != null && context.Request.QueryString["eod"] == "1")
            {
                extractOnDemand = true;
            }

            using (MemoryStream memoryStream = new MemoryStream())
            {
                QCardPdf qCardPdf = new QCardPdf();

                if (isPacket)
                {
                    qCardPdf.CreateQCardPacketPdf(
                        idList,
                        memoryStream,
                        (extractOnDemand) ? (QCardReserved?)QCardReserved.Stop : null,
                        user.UserOptions.AutoPrintQCardEnum);
                }
                else
                {
                    qCardPdf.CreateQCardPdf(
                        qCard,
                        memoryStream,
                        (extractOnDemand) ? (QCardReserved?)QCardReserved.Stop : null,
                        user.UserOptions.AutoPrintQCardEnum);
                }

                memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                context.Response.Clear();
                context.Response.ClearHeaders();
                // Expires set to -1 marks the response as already expired, so browsers do not
                // cache it.
                context.Response.Expires = -1;

                context.Response.ContentType = "Application/pdf";
                context.Response.AppendHeader("Accept-Ranges", "none");
                context.Response.AppendHeader("Accept-Header", memoryStream.Length.ToString("D"));
                // The inline disposition asks the browser to display the PDF, named QCard.pdf,
                // rather than download it.
                context.Response.AppendHeader("Content-Disposition", "inline;filename=\"QCard.pdf\"");
                // The length comes from the finished in-memory PDF, which is why the whole
                // document is built before any header is written.
                context.Response.AppendHeader("Content-Length", memoryStream.Length.ToString("D"));

                using (BinaryWriter writer = new BinaryWriter(context.Response.OutputStream))
                {
                    writer.Write(memoryStream.ToArray());
                    writer.Flush();
                    writer.Close();
                }

                memoryStream.Close();
            }

            // Flush sends the written bytes, and End stops further processing of the request.
            context.Response.Flush();
            context.Response.End();
         }
    }
}
