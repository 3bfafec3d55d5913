/*
 * Concrete query type for choice records; the alias constructor stores its argument in
 * es.JoinAlias.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldSelectiveFieldChoicesQuery : esDocTypeFieldSelectiveFieldChoicesQuery {
        public DocTypeFieldSelectiveFieldChoicesQuery () : base () { }

        public DocTypeFieldSelectiveFieldChoicesQuery (string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
