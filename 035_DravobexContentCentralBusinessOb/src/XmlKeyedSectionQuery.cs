/*
 * Dynamic query for XmlKeyedSection rows. The string constructor sets the alias this query uses
 * when it is joined with others.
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
	public class XmlKeyedSectionQuery : esXmlKeyedSectionQuery
	{
		public XmlKeyedSectionQuery() 
		{

		}
		
		public XmlKeyedSectionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
	}
}
