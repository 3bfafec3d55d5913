/*
 * Typed CategoryLog query; the string constructor sets the alias used when it takes part in a
 * join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CategoryLogQuery : esCategoryLogQuery
	{
	
		public CategoryLogQuery()
		{
		}
		
		public CategoryLogQuery(string joinAlias)
		{
	        this.es.JoinAlias = joinAlias; 
		}		
	}
}
