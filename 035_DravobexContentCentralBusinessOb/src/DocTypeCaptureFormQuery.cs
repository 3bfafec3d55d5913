/*
 * Typed query for DocTypeCaptureForm rows; the string constructor sets the alias used when it
 * joins other queries.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeCaptureFormQuery : esDocTypeCaptureFormQuery
	{
		public DocTypeCaptureFormQuery()
		{
		}

		public DocTypeCaptureFormQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
