/*
 * Typed query for document version files; the string constructor sets the join alias this query
 * uses when joined with others.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class DocumentVersionFileQuery : esDocumentVersionFileQuery
    {
        public DocumentVersionFileQuery()
            : base()
        {
            
        }
        public DocumentVersionFileQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
