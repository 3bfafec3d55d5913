/*
 * Query class for UIThemeStorage rows, with an optional join alias stored in the query's es
 * settings for use when it takes part in a join.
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
	/// Encapsulates a query for a 'UIThemeStorage' table.
	/// </summary>
	
	[Serializable]
	public class UIThemeStorageQuery : esUIThemeStorageQuery
	{
		public UIThemeStorageQuery()
		{
		}
		
		public UIThemeStorageQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
