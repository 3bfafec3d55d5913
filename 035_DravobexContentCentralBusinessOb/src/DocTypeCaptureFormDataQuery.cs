/*
 * Typed query for DocTypeCaptureFormData rows; the string constructor sets the alias used when it
 * takes part in a join.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeCaptureFormDataQuery : esDocTypeCaptureFormDataQuery
	{
		public DocTypeCaptureFormDataQuery()
		{
		}

		public DocTypeCaptureFormDataQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
