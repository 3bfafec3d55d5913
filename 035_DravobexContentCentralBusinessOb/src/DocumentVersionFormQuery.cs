/*
 * Typed query for document version forms; the string constructor sets the join alias this query
 * uses when joined with others.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionFormQuery : esDocumentVersionFormQuery
    {
        public DocumentVersionFormQuery()
            : base()
        {
            
        }
        public DocumentVersionFormQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
