/*
 * Dynamic query for UserMessage rows. The string constructor sets the alias it uses when joined
 * with other queries.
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
	public class UserMessageQuery : esUserMessageQuery
	{
		public UserMessageQuery() 
		{

		}
		
		public UserMessageQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
