/*
 * Typed query for CustomMenuItem rows; the joinAlias constructor sets the alias used when this
 * query is joined into another.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CustomMenuItemQuery : esCustomMenuItemQuery
	{
		public CustomMenuItemQuery()
		{

		}
		
		public CustomMenuItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
