/*
 * Query type for capture status rows; the alias constructor sets the name used when it is joined
 * into another query.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureStatusQuery : esCaptureStatusQuery
	{
		public CaptureStatusQuery()
		{
		}

		public CaptureStatusQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
