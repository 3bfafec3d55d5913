/*
 * Typed query over nonce rows; the alias constructor sets es.JoinAlias so this table can be
 * referenced separately when queries are joined.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [Serializable]
    public class ContentDirectorAuthenticationNonceQuery : esContentDirectorAuthenticationNonceQuery
    {
        public ContentDirectorAuthenticationNonceQuery()
            : base()
        {
        }

        public ContentDirectorAuthenticationNonceQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
    }
}
