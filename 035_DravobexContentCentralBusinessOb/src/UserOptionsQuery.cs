/*
 * Dynamic query for UserOptions rows. The string constructor sets the alias used when this query
 * takes part in a join.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.Resources;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserOptionsQuery : esUserOptionsQuery
	{
		public UserOptionsQuery() 
		{

		}
		
		public UserOptionsQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
