/*
 * Typed Category query; the string constructor stores a join alias in es.JoinAlias, and the other
 * leaves it unset.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;



namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CategoryQuery : esCategoryQuery
	{
	
		public CategoryQuery()
		{
		}
		
		public CategoryQuery(string joinAlias)
		{
	        this.es.JoinAlias = joinAlias; 
		}		
	}
}
