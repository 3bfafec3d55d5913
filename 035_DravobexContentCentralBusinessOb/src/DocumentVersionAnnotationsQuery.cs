/*
 * Typed dynamic query for DocumentVersionAnnotations rows, created empty or with a join alias.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentVersionAnnotations' table
	/// </summary>
	
	[Serializable]
	public class DocumentVersionAnnotationsQuery : esDocumentVersionAnnotationsQuery
	{	
		public DocumentVersionAnnotationsQuery()
		{
		}
		
		public DocumentVersionAnnotationsQuery(string joinAlias)
		{
			// Sets the alias this query carries when it takes part in a join.
			this.es.JoinAlias = joinAlias;
		}
	}
	
}
