// Stand-in for EpicorRestAPI.EpicorResponseObject: the status, raw body and parsed JSON of one reply.
using System;
using System.Net;
using Newtonsoft.Json.Linq;

namespace EpicorRestAPI
{
	public class EpicorResponseObject
	{
		public EpicorResponseObject(HttpStatusCode status, string body)
		{
			ResponseStatus = status;
			ResponseBody = body;
			try
			{
				ResponseData = string.IsNullOrWhiteSpace(body) ? null : JToken.Parse(body);
			}
			catch (Exception ex)
			{
				// A body that is not JSON (an HTML error page, say) keeps the parser's message.
				ResponseError = ex.Message;
			}
		}

		public HttpStatusCode ResponseStatus { get; private set; }

		public string ResponseBody { get; private set; }

		/// <summary>The JSON the server sent, read dynamically by the callers (value, ErrorMessage...).</summary>
		public dynamic ResponseData { get; private set; }

		public string ResponseError { get; private set; }

		public bool IsErrorResponse => (int)ResponseStatus < 200 || (int)ResponseStatus > 299;
	}
}
