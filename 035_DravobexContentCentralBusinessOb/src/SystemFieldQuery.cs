/*
 * Query class for SystemField rows. The second constructor sets the alias by which this query is
 * referred to when it is joined with others.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a query for a 'SystemField' table.
	/// </summary>
	
	[Serializable]
	public class SystemFieldQuery : esSystemFieldQuery
	{
		public SystemFieldQuery()
		{
		}
		
		public SystemFieldQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
