/*
 * Body of a document list export request; it carries only the output format, as a string.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Requests
{
	public class DocumentListExportRequest
	{
		public string Format { get; set; }
	}
}
