/*
 * Result of an export request: whether it runs asynchronously, a message and the result count.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	public class DocumentListExportResponseDto
	{
		public bool IsAsync { get; set; }
		public string Message { get; set; }
		public int ResultCount { get; set; }
	}
}
