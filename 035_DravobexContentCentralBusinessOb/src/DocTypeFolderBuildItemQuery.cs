/*
 * Query type for folder-build items: the collection uses the parameterless constructor, and the
 * alias constructor sets JoinAlias so the query can take part in joins.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{   
    using System;
    #region Using Directives
    using EntitySpaces.Core;
    using EntitySpaces.Interfaces;
    #endregion

	/// <summary>
	/// Encapsulates the 'DocTypeFolderBuildItemQuery'
	/// </summary>
    [Serializable]
	public class DocTypeFolderBuildItemQuery : esDocTypeFolderBuildItemQuery
	{
        #region Constructors

        public DocTypeFolderBuildItemQuery()
		{
		}

		public DocTypeFolderBuildItemQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
		
        #endregion
	}
}
