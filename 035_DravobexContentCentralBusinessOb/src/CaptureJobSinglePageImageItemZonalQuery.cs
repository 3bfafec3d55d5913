/*
 * Query type for zonal value rows; its alias constructor sets the name used when this table is
 * joined into another query.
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
	public class CaptureJobSinglePageImageItemZonalQuery : esCaptureJobSinglePageImageItemZonalQuery
	{
		public CaptureJobSinglePageImageItemZonalQuery()
		{
		}

		public CaptureJobSinglePageImageItemZonalQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
