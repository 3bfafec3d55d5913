/*
 * Dynamic query for ViewState rows. The string constructor sets the alias used when the query is
 * joined with others.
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
	public class ViewStateQuery : esViewStateQuery
	{
		public ViewStateQuery() 
		{

		}
		
		public ViewStateQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
