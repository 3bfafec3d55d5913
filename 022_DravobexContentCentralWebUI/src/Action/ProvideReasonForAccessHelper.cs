using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Action
{
	/// <summary>
	/// Records a reason given for opening documents as a minor version of each, so the document
	/// history shows who gave which reason.
	/// </summary>
	public static class ProvideReasonForAccessHelper
	{
		public const string ReasonKey = "ReasonForAccess";

		public static void CreateReasonForAccessMinorVersion(NameValueCollection formData, List<Guid> documentIds, string domainUserName, string reason)
		{
			foreach (Guid documentId in documentIds ?? new List<Guid>())
			{
				DocumentVersion version = DocumentVersion.AddNewMinor(documentId, domainUserName, DocumentVersion.ActionEnum.ReasonForAccess, false);
				version.XmlKeyValuePairs = Document.FieldsByNameToXml(new Dictionary<string, string> { { ReasonKey, reason ?? string.Empty } });
				version.Save();
			}
		}
	}
}
